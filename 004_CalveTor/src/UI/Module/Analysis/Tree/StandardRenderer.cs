/*
 * Draws tree rows and supplies the measurements PositionManager uses for layout. MeasureIndent and
 * MeasureTreeNode give a node's left offset and size from its depth, text and images.
 * GetClickPosition walks the same left-to-right sequence of indent, expand image, checkbox and
 * text to classify a click x. DrawTreeNode paints the row background, images, text, a position
 * marker from ITreeInfo and an optional extra button, and RenderTreeNodeRow adds the ancestor
 * connector lines.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.Global;

namespace CalveTor.UI.Module.Analysis.Tree
{
    public class StandardRenderer : IRenderer
    {
        private TreeStyleInfo _treeStyleInfo = null;
        /// <summary>
        /// LeftSep and RightSep pad the measured text width; LeftSep also offsets the click test
        /// and the connector lines.
        /// </summary>
        private const int LeftSep = 4;
        private const int RightSep = 4;   //图像和文本的右边距
        private const int ImageSep = 2;    //图像和文本左边距
        public StandardRenderer(TreeStyleInfo treeStyleInfo)
        {
            this._treeStyleInfo = treeStyleInfo;
        }

        #region IRenderer implementation

        /// <summary>
        /// Clears the whole surface to the window color; clip is not used.
        /// </summary>
        public void RenderBackground(Graphics g, Rectangle clip)
        {           
            g.Clear(SystemColors.Window);
        }

        /// <summary>
        /// Depth times the style's Indent, so depth 2 with Indent 16 gives 32; returns 0 for a null
        /// node or a missing style.
        /// </summary>
        public int MeasureIndent(TreeNode node)
        {
            if (node != null && _treeStyleInfo != null)
                return node.Depth * _treeStyleInfo.Indent;
            return 0;
        }

        /// <summary>
        /// Width is the text width plus both separators, plus the expand image and its gap when
        /// present, plus the checkbox and its gap when shown. Height is the taller of text and
        /// checkbox, plus TextVerticalSep. Text 60 wide with a 12-wide expand image and no checkbox
        /// gives 60 + 4 + 4 + 2 + 12 = 82.
        /// </summary>
        public Size MeasureTreeNode(TreeNode treeNode, ITreeInfo iTreeInfo)
        {
            SizeF measuredSizeF = FontManager.CurrentFont.MeasureString(treeNode.Text, treeNode.Font);

            int width = (int)(measuredSizeF.Width) + LeftSep + RightSep;
            int height = (int)(measuredSizeF.Height);

            if (treeNode.ExpandCollapseImage != null)
            {
                Size image = iTreeInfo.CallBackGetExpandCollapseImageSize();
                width = width + ImageSep + image.Width;
            }

            if (treeNode.CheckBoxSelectImage != null && treeNode.BShowCheckBox)
            {
                Size checkImage = iTreeInfo.CallBackGetCheckBoxImageSize();
                width = width + ImageSep + checkImage.Width;
                height = Math.Max(height, checkImage.Height);
            }
            height = height + _treeStyleInfo.TextVerticalSep;
            return new Size(width, height);
        }

        /// <summary>
        /// Classifies x by walking the row left to right. Before the indent it is Node. Inside the
        /// DPI-scaled expand image, made 4 pixels narrower when a checkbox is shown, it is
        /// ExpandButton for catalogs and Node for leaves. Next comes the checkbox zone, then the
        /// text width (Text), and anything beyond is Node.
        /// </summary>
        public EPosition GetClickPosition(ITreeInfo iTreeInfo, TreeNode treeNode, int x)
        {
            Size expandImage = iTreeInfo.CallBackGetExpandCollapseImageSize();
            Size checkBoxImage = iTreeInfo.CallBackGetCheckBoxImageSize();
            int dx=iTreeInfo.CallBackGetWorkRectangle().X+LeftSep + MeasureIndent(treeNode);
            // right is the work-area right minus the extra button and scrollbar widths; clicks
            // past it on rows showing an extra button count as Node.
            int right = iTreeInfo.CallBackGetWorkRectangle().X + iTreeInfo.CallBackGetWorkRectangle().Width-iTreeInfo.CallBackGetExtraButtonImageSize().Width-iTreeInfo.CallBackGetScrollWidth();
            // MeasureIndent returns 0 for a null node, so the null check can come after it.
            if (x < dx || treeNode == null) return EPosition.Node;
            dx = dx + DPIHelper.Instance.GetDPIValue(expandImage.Width) + ImageSep;
            if (treeNode.BShowCheckBox)
                dx -= 4;
            if (x < dx)
            {
                if (treeNode.IsCatalog)
                {
                    return EPosition.ExpandButton;
                }
                else
                {
                    return EPosition.Node;
                }
            }
            else
            {
                if (checkBoxImage.Width != 0 && treeNode.BShowCheckBox) dx = dx + DPIHelper.Instance.GetDPIValue(checkBoxImage.Width) + ImageSep;
                if (x < dx)
                {
                    return EPosition.CheckBox;
                }
                else
                {
                    if (treeNode.ShowExtraButton && x > right)
                    {
                        return EPosition.Node;
                    }
                    SizeF measuredSizeF = FontManager.CurrentFont.MeasureString(treeNode.Text, treeNode.Font);
                    dx += Convert.ToInt32(measuredSizeF.Width);
                    if (x < dx)
                    {
                        return EPosition.Text;
                    }
                    else
                    {
                        return EPosition.Node;
                    }
                }
            }
        }

        /// <summary>
        /// Paints one row, advancing x left to right: background by focus, selection or
        /// extra-button state, then expand image, checkbox, text, position marker and extra button.
        /// Any exception is logged and the rest of the row is skipped.
        /// </summary>
        public void DrawTreeNode(Graphics g, ITreeInfo treeInfo, TreeNode treeNode, Rectangle nodeRectangle, Rectangle bgRectangle)
        {
            try
            {
                TreeExtraButton extraButton = treeInfo.CallBackGetExtraButton(treeNode);
                if (treeNode.Focused)
                {
                    // Reports the focused row's background rectangle back to the tree.
                    treeInfo.CallBackSetFocusedNodeRect(bgRectangle);
                }
                if (treeNode.Focused || treeNode.Selected)
                {
                    g.FillRectangle(treeInfo.CallBackGetRowSelectedBrush(), bgRectangle);
                    g.DrawRectangle(_treeStyleInfo.BorderPen, bgRectangle);
                }
                else
                {
                    if (extraButton != null)
                    {
                        g.FillRectangle(_treeStyleInfo.BrushRowMouseOn, bgRectangle);
                    }
                }
                int x = nodeRectangle.X + _treeStyleInfo.PaddingLeft;


                Image image = treeNode.ExpandCollapseImage;
                int imageHeight = DPIHelper.Instance.GetDPIValue(image.Height);
                int imageWidth = DPIHelper.Instance.GetDPIValue(image.Width);
                if (treeNode.IsCatalog)
                {
                    //绘制显性白印图片 展开收起图片
                    g.DrawImage(image, new Rectangle(x + 1, nodeRectangle.Y + (nodeRectangle.Height - imageHeight) / 2 + _treeStyleInfo.ExpandImageAddValue * 2, imageWidth, imageHeight));
                }
                // x advances past the expand image width even for leaves, where no image is drawn,
                // so text on both kinds of row starts after the same gap.
                x = x + imageWidth + _treeStyleInfo.ImageSep;

                if (treeNode.BShowCheckBox)
                {
                    image = treeNode.Hovered ? treeNode.CheckBoxHoverImage : treeNode.CheckBoxImage;
                    if (image != null)
                    {
                        x = x + _treeStyleInfo.CheckedBoxLeftAddValue;
                        imageHeight = DPIHelper.Instance.GetDPIValue(image.Height);
                        imageWidth = DPIHelper.Instance.GetDPIValue(image.Width);
                        //绘制对号
                        Rectangle rectangleImage = new Rectangle(x, nodeRectangle.Y + (nodeRectangle.Height - imageHeight) / 2 + _treeStyleInfo.ExpandImageAddValue * 2, imageWidth, imageHeight);
                        g.DrawImage(image, rectangleImage);
                        x = x + imageWidth;
                    }
                }
                Font font = treeNode.IsCatalog ? _treeStyleInfo.CategoryNodeFont : _treeStyleInfo.LeafNodeFont;

                string strTextNow = treeNode.Text;
                TreeNodePositionInfo info = treeInfo.CallBackGetTreeNodePositionInfo();
                // Marker for the node whose Id matches the tree's current position info. Type 1
                // draws a line near the top of the row, type 2 on a catalog prefixes a space and
                // switches font, and type 3 draws a line near the bottom.
                if (info != null && info.MyTreeNode != null && info.MyTreeNode.Id == treeNode.Id)
                {
                    if (info.PositionType == 1)
                    {
                        Point p1 = new Point(bgRectangle.Location.X, bgRectangle.Location.Y + 2);
                        Point p2 = new Point(bgRectangle.X + bgRectangle.Size.Width-2, bgRectangle.Y + 2);
                        g.DrawLine(PenManager.Pen_153_153_153, p1, p2);
                    }
                    else if (info.PositionType == 2 && treeNode.IsCatalog)
                    {
                        strTextNow = " " + strTextNow;
                        font = FontHelper.GetCurrentFont(true, true, false);
                    }
                    else if (info.PositionType == 3)
                    {
                        Point p1 = new Point(bgRectangle.X, bgRectangle.Y + bgRectangle.Size.Height - 2);
                        Point p2 = new Point(bgRectangle.X + bgRectangle.Size.Width - 1, bgRectangle.Y + bgRectangle.Size.Height - 2);
                        g.DrawLine(PenManager.Pen_153_153_153, p1, p2);
                    }
                }

                int offsetRight = 0;
                if (extraButton != null)
                {
                    offsetRight = extraButton.Width;
                }
                // The text box starts 2 pixels right of the images and is narrowed by the extra
                // button's width.
                Rectangle rectangleText = new Rectangle(x + 2, bgRectangle.Y + _treeStyleInfo.TextVerticalSep, bgRectangle.Right - x + 2 - offsetRight, bgRectangle.Height);
                g.DrawString(strTextNow, font, treeNode.Selected ? _treeStyleInfo.BrushSelectText : _treeStyleInfo.BrushNormalText, rectangleText, _treeStyleInfo.FormatText);

                // ShowTip is set when the drawn text's measured width exceeds the text box width.
                int stringWidth = MeasureString(g, strTextNow, font);
                if (stringWidth > rectangleText.Width)
                    treeNode.ShowTip = true;
                else
                    treeNode.ShowTip = false;

                // Outlines button-style nodes with a box sized to the measured text.
                if (treeNode.IsButton)
                {
                    
                    SizeF measuredSizeF = FontManager.CurrentFont.MeasureString(strTextNow, treeNode.Font);
                    Rectangle rec = new Rectangle(rectangleText.X, rectangleText.Y, Convert.ToInt32(measuredSizeF.Width), Convert.ToInt32(measuredSizeF.Height));
                    g.DrawRectangle(PenManager.Pen_153_153_153, rec);
                }

                if (extraButton != null)
                {
                    // The extra button is placed at the row's right edge and drawn after
                    // everything else.
                    Point tagetPoint = new Point(bgRectangle.Right - extraButton.Width, bgRectangle.Y);
                    extraButton.SetLocation(tagetPoint);
                    extraButton.DrawButton(g);
                }
            }
            catch (System.Exception ex)
            {
                LogUtility.LogTreeMessage("StandardRenderer DrawTreeNode:" + ex.Message);
            }
        }

        private int MeasureString(Graphics g, string text, Font font)
        {
            return Convert.ToInt32(g.MeasureString(text, font).Width);
        }

        /// <summary>
        /// Draws dotted vertical connector lines spanning the row's height, one for each ancestor
        /// that is not the last child of its parent, placed at that ancestor's indent plus LeftSep.
        /// nodeRectangle is not used.
        /// </summary>
        public void RenderTreeNodeRow(Graphics g, TreeNode treeNode, Rectangle nodeRectangle, Rectangle rowRectangle)
        {
            TreeNode p = treeNode.BrotherNodes.ParentNode;

            using (Brush grayBrush = new HatchBrush(HatchStyle.Percent50, SystemColors.Window, SystemColors.GrayText))
            {
                using (Pen connectingLinePen = new Pen(grayBrush))
                {
                    for (; p != null; p = p.BrotherNodes.ParentNode)
                    {
                        // An ancestor's line continues only while more siblings follow it.
                        bool drawLine = p.Index != (p.BrotherNodes.Count - 1);
                        if (drawLine)
                        {
                            g.DrawLine(connectingLinePen, new Point(p.Depth * _treeStyleInfo.Indent + LeftSep, rowRectangle.Y), new Point(p.Depth * _treeStyleInfo.Indent + LeftSep, rowRectangle.Bottom));
                        }
                    }
                }
            }
        }  
        #endregion
    }
}
