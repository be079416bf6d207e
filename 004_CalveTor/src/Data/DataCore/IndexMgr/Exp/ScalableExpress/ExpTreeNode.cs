/*
 * One node of a parsed expression tree: its text, its Mark token, two child slots for subtrees, an
 * nsqrtParam number and an isUsed flag.
 */
using System.Collections.Generic;

namespace CalveTor.Data.DataCore.IndexMgr.Exp.ScalableExpress
{
    /// <summary>
    /// 表达式树的节点，它有一个左枝和一个右枝。
    /// 这些树枝，既有可能是一个符号（操作数、操作符等），也可能是另一颗表达式树。
    /// </summary>
    public class ExpTreeNode
    {
        public string exp;
        /// <summary>
        /// ALGEBRA、Comma、FUNC、LRP、NUM、OPER
        /// </summary>
        public Mark value;

        /// <summary>
        /// 特别注意：当为SIN等单目函数时，node只会有childs[0]，不会有childs[1]
        /// </summary>
        public List<ExpTreeNode> childs = new List<ExpTreeNode>();

        public double nsqrtParam = 0;

        public bool isUsed;

        /// <summary>
        /// Indexing childs[0] or childs[1] needs these two pre-added slots; with an empty list that
        /// indexing would throw ArgumentOutOfRangeException.
        /// </summary>
        public ExpTreeNode()
        {
            //初始化node
            childs.Add(null);
            childs.Add(null);
            isUsed = false;
        }
    }
}
