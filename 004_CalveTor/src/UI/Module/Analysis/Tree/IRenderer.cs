using System.Drawing;

namespace CalveTor.UI.Module.Analysis.Tree
{
    /// <summary>
    /// Measures, draws and hit-tests the nodes of the drawn tree.
    /// </summary>
    public interface IRenderer
    {
        int MeasureIndent(TreeNode node);

        Size MeasureTreeNode(TreeNode treeNode, ITreeInfo iTreeInfo);

        EPosition GetClickPosition(ITreeInfo iTreeInfo, TreeNode treeNode, int x);

        void DrawTreeNode(Graphics g, ITreeInfo treeInfo, TreeNode treeNode, Rectangle nodeRectangle, Rectangle bgRectangle);
    }
}
