/*
 * Defines the contracts between a tree control and its host. ITreeEvent receives node events, and
 * ITreeInfo is queried for layout, brushes, image sizes and scroll state.
 */
using System;
using System.Drawing;

namespace CalveTor.UI.Module.Analysis.Tree
{
    /// <summary>
    /// The values are powers of two, so X | Width = 5 marks two changed coordinates, while None = 0
    /// marks none.
    /// </summary>
    [Flags]
    public enum Coordinates
    {
        None = 0,
        X = 1,
        Y = 2,
        Width = 4,
        Height = 8
    }

    public interface ITreeEvent
    {
        void OnSelectNodeChanged(TreeNode treeNode);
        void OnNodeExpanding(TreeNode treeNode);
        void OnNodeRightClick(TreeNode treeNode);
        void OnNodeDoubleClicked(TreeNode treeNode);
    }

    /// <summary>
    /// The tree pulls sizes, brushes, styles and the root collection through these calls, and
    /// pushes scroll ranges, offsets, cursor style and the focused-node rectangle back to the host.
    /// </summary>
    public interface ITreeInfo
    {
        TreeNodeCollection CallBackGetRootCollection();

        void CallBackRefreshScrollMax(int scrollMaxX, int scrollMaxY);

        void CallBackRefreshScroll(int scrollX, int scrollY);

        int CallBackGetSingleHeight();

        Brush CallBackGetRowSelectedBrush();

        Brush CallBackGetTextBrush(int type);

        Rectangle CallBackGetWorkRectangle();

        StringFormat CallBackGetTextFormat();

        Size CallBackGetCheckBoxImageSize();

        Size CallBackGetExpandCollapseImageSize();

        Size CallBackGetExtraButtonImageSize();

        int CallBackGetHScrollHeight();

        int CallBackGetScrollWidth();

        TreeNodePositionInfo CallBackGetTreeNodePositionInfo();

        TreeStyleInfo CallBackGetTreeStyleInfo();

        TreeExtraButton CallBackGetExtraButton(TreeNode node);

        bool CallBackIsShowExtraButton();

        void CallBackChangeMouseStyle(bool status);

        void CallBackSetFocusedNodeRect(Rectangle rect);  
    }

    /// <summary>
    /// Default is 0, so an unset value reads as Default.
    /// </summary>
    public enum PortfolioChangeNotify
    {
        Default,
        Add,
        Change,
        Delete
    }
}
