/*
 * Draws and drives a drill-down picker: a breadcrumb row of fixed-size tabs above a grid of items,
 * inside a border with a gap over BreadRect. Assigning ValueTabTextList stores the root list and
 * resets the breadcrumb to one placeholder tab with ID "select", which stays last. Clicking an
 * item with children inserts a crumb for it before the placeholder and shows the children;
 * clicking a leaf raises ItemSelected. Clicking an earlier crumb removes it and every crumb after
 * it, then rebuilds the shown list by walking from the root through the crumbs that remain. After
 * each change LayOut positions everything and reports the size it wants through AutoSizeChanged.
 */
using CalveTor.UI.Base;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Analysis.Table;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace CalveTor.UI.Module.StockDevice.NewTemplate
{
    /// <summary>
    /// 节点模板选股图形
    /// </summary>
    public class NodeTemplateChart : ChartBase
    {
        #region 外部事件

        /// <summary>
        /// 选择项目事件
        /// </summary>
        /// <param name="selectedTabText"></param>
        public delegate void ItemSelectedHandler(TabText selectedTabText);

        /// <summary>
        /// 选择项目事件
        /// </summary>
        public event ItemSelectedHandler ItemSelected;

        #endregion

        #region 外部或内部执行方法

        /// <summary>
        /// 自动大小调整事件
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public delegate void AutoSizeChangeHandler(int width, int height);

        /// <summary>
        /// 自动大小调整事件
        /// </summary>
        public event AutoSizeChangeHandler AutoSizeChanged;

        #endregion

        #region 变量

        /// <summary>
        /// 内容栏
        /// </summary>
        TabTextControlChart tabTextControl;

        /// <summary>
        /// 头部高度
        /// </summary>
        int headerHeight = 20;

        /// <summary>
        /// 头部宽度
        /// </summary>
        int headerWidth = 80;

        /// <summary>
        /// 头部
        /// </summary>
        List<TabText> headTabTextList = new List<TabText>();

        /// <summary>
        /// 整个数据源
        /// </summary>
        List<TabText> sourceTabTextList = new List<TabText>();

        /// <summary>
        /// 选择面包屑区域
        /// </summary>
        private Rectangle breadRect;

        #endregion

        #region 构造函数

        /// <summary>
        /// 节点模板选股图形
        /// </summary>
        public NodeTemplateChart(Control pControl)
        {
            this.ParentControl = pControl;

            // The item grid uses fixed 240-pixel cells with 25-pixel rows, no header column and no
            // borders of its own; the frame is drawn by DrawBackground instead.
            this.tabTextControl = new TabTextControlChart(pControl);
            this.tabTextControl.ContextHeight = 25;
            this.tabTextControl.HeaderWidth = 0;
            this.tabTextControl.IsFillTextRect = true;
            this.tabTextControl.IsFixWidth = true;
            this.tabTextControl.FixWidth = 240;

            this.tabTextControl.IsDrawBottomLine = false;
            this.tabTextControl.IsDrawLeftLine = false;
            this.tabTextControl.IsDrawTopLine = false;
            this.tabTextControl.IsDrawRightLine = false;
            this.tabTextControl.MouseDownClick += tabTextControl_MouseDownClick;

            // Adding the grid to Charts makes it part of this chart; its position is set later by
            // LayOut.
            this.Charts.Add(this.tabTextControl);
        }

        /// <summary>
        /// 内容栏选择
        /// </summary>
        /// <param name="tabTextControlChart"></param>
        /// <param name="location"></param>
        /// <param name="selectedTabText"></param>
        private void tabTextControl_MouseDownClick(TabTextControlChart tabTextControlChart, Point location, TabText selectedTabText)
        {
            if (selectedTabText == null) return;

            if (selectedTabText.ChildTabTextList.Count > 0)
            {
                //还有下级
                TabText newTab = new TabText();
                // The crumb stores the item's Tag as a string in ID, and OnMouseDown later matches
                // that ID against the Tag.ToString() of items to find the way back down. An item
                // without a Tag gets an empty ID.
                newTab.ID = selectedTabText.Tag == null ? "" : selectedTabText.Tag.ToString();
                newTab.Text = selectedTabText.Text;
                // Inserting at Count - 1 keeps the placeholder last: [请选择] becomes [A, 请选择], then
                // [A, B, 请选择]. This only works once ValueTabTextList has been assigned and the
                // placeholder exists.
                this.headTabTextList.Insert(this.headTabTextList.Count - 1, newTab);
                // The grid now shows only the children; the root list stays in sourceTabTextList
                // for the walk in OnMouseDown.
                this.tabTextControl.ContextList = selectedTabText.ChildTabTextList;
                this.LayOut();
            }
            else
            {
                //没有下级,直接选择
                this.IsAutoClose = true;
                // IsAutoClose is set to true just before ItemSelected is raised, and nothing in
                // this class sets it back to false.
                if (this.ItemSelected != null)
                {
                    this.ItemSelected(selectedTabText);
                }
            }


        }

        #endregion


        #region 绘制方法

        /// <summary>
        /// 绘制背景
        /// </summary>
        /// <param name="graphics"></param>
        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);


            // The top edge is drawn in two pieces, Left to BreadRect.Left and BreadRect.Right to
            // Right, which leaves the span of BreadRect open.
            graphics.DrawLine(PenManager.Pen_210_210_210, this.Left, this.Top, this.BreadRect.Left, this.Top);
            graphics.DrawLine(PenManager.Pen_210_210_210, this.BreadRect.Right, this.Top, this.Right, this.Top);

            graphics.DrawLine(PenManager.Pen_210_210_210, this.Left, this.Top, this.Left, this.Bottom);
            graphics.DrawLine(PenManager.Pen_210_210_210, this.Right, this.Top, this.Right, this.Bottom);

            // The bottom edge is drawn at Bottom - 1 so it falls inside the chart's area.
            graphics.DrawLine(PenManager.Pen_210_210_210, this.Left, this.Bottom - 1, this.Right, this.Bottom - 1);

            // The breadcrumbs exist once a source list is set; the chart is painted before that.
            if (this.headTabTextList.Count == 0) return;

            //绘制头部
            graphics.DrawLine(PenManager.Pen_249_107_39,
                this.headTabTextList[0].ClientRect.Left,
                this.headTabTextList[0].ClientRect.Top,
                this.headTabTextList[0].ClientRect.Left,
                this.headTabTextList[0].ClientRect.Bottom);

            //绘制头部
            for (int i = 0; i < this.headTabTextList.Count - 1; i++)
            {
                // Every crumb except the last gets top, right and bottom edges plus centred text
                // lowered by 2 pixels. Together with the single left edge drawn above for the
                // first crumb, this outlines the row as joined boxes.
                TabText tabText = this.headTabTextList[i];

                graphics.DrawLine(PenManager.Pen_249_107_39, tabText.ClientRect.Left, tabText.ClientRect.Top, tabText.ClientRect.Right, tabText.ClientRect.Top);
                graphics.DrawLine(PenManager.Pen_249_107_39, tabText.ClientRect.Right, tabText.ClientRect.Top, tabText.ClientRect.Right, tabText.ClientRect.Bottom);

                graphics.DrawLine(PenManager.Pen_249_107_39, tabText.ClientRect.Left, tabText.ClientRect.Bottom, tabText.ClientRect.Right, tabText.ClientRect.Bottom);


                Rectangle textRect = new Rectangle(
                            tabText.ClientRect.Left,
                            tabText.ClientRect.Top + 2,
                            tabText.ClientRect.Width,
                            tabText.ClientRect.Height);

                graphics.DrawString(tabText.Text,
                    FontHelper.GetCurrentFont(false, true),
                    BrushManager.Brush_249_108_37,
                    textRect,
                    FontHelper.GetStringFormat(FontHelper.Anthor.Center));
            }

            // The last tab, normally the placeholder, has no bottom edge. Instead a line runs from
            // its right corner to Right - 10, so it stands open over the grid. With three tabs at
            // Left 0, the last spans 170 to 250 and the line runs from 250 to Right - 10.
            TabText lastTabText = this.headTabTextList[this.headTabTextList.Count - 1];

            graphics.DrawLine(PenManager.Pen_249_107_39, lastTabText.ClientRect.Left, lastTabText.ClientRect.Top, lastTabText.ClientRect.Right, lastTabText.ClientRect.Top);
            graphics.DrawLine(PenManager.Pen_249_107_39, lastTabText.ClientRect.Right, lastTabText.ClientRect.Top, lastTabText.ClientRect.Right, lastTabText.ClientRect.Bottom);
            
            //最后一个
            graphics.DrawLine(PenManager.Pen_249_107_39, lastTabText.ClientRect.Right, lastTabText.ClientRect.Bottom,this.Right - 10, lastTabText.ClientRect.Bottom);
            
            Rectangle lastTextRect = new Rectangle(
                            lastTabText.ClientRect.Left,
                            lastTabText.ClientRect.Top + 2,
                            lastTabText.ClientRect.Width,
                            lastTabText.ClientRect.Height);

            graphics.DrawString(lastTabText.Text,
                FontHelper.GetCurrentFont(false, true),
                BrushManager.Brush_249_108_37,
                lastTextRect,
                FontHelper.GetStringFormat(FontHelper.Anthor.Center));
        }

        #endregion

        #region 属性

        /// <summary>
        /// 获或设置
        /// </summary>
        public List<TabText> ValueTabTextList
        {
            get
            {
                return this.tabTextControl.ContextList;
            }
            set
            {
                // Assigning a list restarts navigation. The grid shows the new root, the root is
                // kept for later walks, and the breadcrumb is cut down to the placeholder whose ID
                // "select" stops the removal loop in OnMouseDown.
                this.tabTextControl.ContextList = value;
                this.sourceTabTextList = value;
                this.headTabTextList.Clear();
                this.headTabTextList.Add(new TabText() { Text = "请选择", ID = "select" });

                this.LayOut();
            }
        }

        /// <summary>
        /// 获取或设置选择区域
        /// </summary>
        public Rectangle BreadRect
        {
            get
            {
                return this.breadRect;
            }
            set
            {
                this.breadRect = value;
                // This only repaints; DrawBackground uses the rectangle to leave a gap in the top
                // border.
                this.InvalidateRegion(this);
            }
        }

        /// <summary>
        /// 是否自动关闭
        /// </summary>
        public bool IsAutoClose { get; set; }

        /// <summary>
        /// 获取或设置文本显示位置
        /// </summary>
        public FontHelper.Anthor FontAnthor
        {
            get
            {
                return this.tabTextControl.FontAnthor;
            }
            set
            {
                this.tabTextControl.FontAnthor = value;
            }
        }


        #endregion

        #region 重载

        /// <summary>
        /// 鼠标down
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);

            int headIndex = -1;
            // Only crumbs before the placeholder are hit-tested, so clicking the placeholder does
            // nothing.
            for (int i = 0; i < this.headTabTextList.Count - 1; i++)
            {
                TabText tabText = this.headTabTextList[i];
                if (!tabText.ClientRect.Contains(e.Location))
                {
                    continue;
                }

                headIndex = i;

                break;
            }
            if (headIndex == -1) return;

            //删除后面的
            for (int i = headIndex; i < this.headTabTextList.Count - 1; i++)
            {
                // Removes the clicked crumb and all crumbs after it up to the placeholder; i--
                // keeps i on the same slot after each RemoveAt. Clicking B in [A, B, 请选择] leaves
                // [A, 请选择], and clicking A leaves [请选择]. Either way the grid returns to the list
                // the clicked crumb was picked from.
                TabText tabText = this.headTabTextList[i];
                if (tabText.ID == "select")
                {
                    break;
                }
                this.headTabTextList.RemoveAt(i);
                i--;
            }

            //获取当前的值
            if (this.headTabTextList.Count > 1)
            {
                // Walks down from the root: for each remaining crumb, the item whose Tag string
                // equals the crumb's ID supplies the next list. Items with a null Tag are skipped.
                // If nothing matches, the next list is null, the walk stops and the grid keeps its
                // current list.
                List<TabText> currentList = this.sourceTabTextList;
                for (int h = 0; h < this.headTabTextList.Count - 1 && currentList != null; h++)
                {
                    string selectID = this.headTabTextList[h].ID;
                    List<TabText> nextList = null;
                    foreach (TabText tabText in currentList)
                    {
                        if (tabText.Tag == null) continue;
                        if (tabText.Tag.ToString() != selectID) continue;

                        nextList = tabText.ChildTabTextList;
                        break;
                    }
                    currentList = nextList;
                }
                if (currentList != null) this.tabTextControl.ContextList = currentList;
            }
            else
            {
                // With only the placeholder left, the grid goes back to the root list.
                this.tabTextControl.ContextList = this.sourceTabTextList;

            }



            // Lays out again so the shorter breadcrumb and the new list get positions, and a new
            // size may be requested.
            this.LayOut();



        }

        /// <summary>
        /// 大小发生改变
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // Layout depends on Left, Top and Width, so it is redone on every size change. LayOut
            // raises AutoSizeChanged only when the size it wants differs from the current one.
            this.LayOut();
        }

        #endregion

        #region 私有方法


        /// <summary>
        /// 布局
        /// </summary>
        void LayOut()
        {
            // Crumbs are placed left to right from Left + 10 at Top + 10, each 80 by 20, so
            // offsetX ends at Left + 10 + 80 × count.
            int offsetX = this.Left + 10;

            //定义头部
            for (int i = 0; i < this.headTabTextList.Count; i++)
            {
                TabText tab = headTabTextList[i];
                tab.ClientRect = new Rectangle(offsetX, this.Top + 10, this.headerWidth, this.headerHeight);
                offsetX += this.headerWidth;
            }

            // The grid starts 5 pixels below the crumbs, or at 5 when there are none, and is 2
            // pixels narrower than the chart.
            this.tabTextControl.ClientRectangle = new Rectangle(
                this.Left + 1,
                this.headTabTextList.Count == 0 ? 5 : this.headTabTextList[0].ClientRect.Bottom + 5,
                this.Width - 2,
                this.tabTextControl.TabHeight);

            this.tabTextControl.Refresh();

            this.InvalidateRegion(this);


            // 如果 自动调整大小
            int height = this.tabTextControl.TabHeight + this.headerHeight + 20;
            int width = offsetX + 10;
            if (width < 500) width = 500;

            // A size that is already applied is not requested again.
            if (height == this.Height && width == this.Width) return;

            if (this.AutoSizeChanged != null) this.AutoSizeChanged(width, height);
        }


        #endregion


        #region 销毁窗口

        /// <summary>
        /// 释放
        /// </summary>
        public override void Dispose()
        {
            // Detaches from the grid's click event before base.Dispose runs.
            this.tabTextControl.MouseDownClick -= tabTextControl_MouseDownClick;

            base.Dispose();
        }

        #endregion
    }
}
